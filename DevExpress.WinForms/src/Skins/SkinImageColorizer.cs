/*
 * Recolors single colors and whole bitmaps toward a mask color. ConvertColor picks a hue-based,
 * color-based or smart-blending formula by colorization mode. The hue and color formulas use
 * luminosity and saturation helpers over a double-valued RGB color. Smart blending multiplies
 * light colors by the mask and luminosity-maps the rest. Images are converted pixel by pixel
 * through locked bitmap data, after being cloned or redrawn into a 24- or 32-bit format. The
 * conversions run on a replaceable Default instance, and static fields hold the base and current
 * color scheme names.
 */
namespace DevExpress.Skins {
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.InteropServices;
    using System.Drawing.Imaging;
    using System.Security.Permissions;
    using DevExpress.Skins.Info;
    using DevExpress.Utils.Drawing;
    using DevExpress.Utils.Drawing.Helpers;
    using System.Security;
    using DevExpress.Utils.Colors;
    using DevExpress.LookAndFeel;

    public class SkinImageColorizer {
        static string baseSchemeName = string.Empty;
        static string currentSchemeName = string.Empty;

        /// <summary>
        /// RGB held as doubles in 0..1 inside a three-element array, so channels can be addressed
        /// by index: 0 is R, 1 is G and 2 is B.
        /// </summary>
        internal class ColorF {
            public static ColorF FromColor(Color c) {
                ColorF res = new ColorF();
                res.AssignColor(c);
                return res;
            }
            public void AssignColor(Color c) {
                R = c.R / 255.0;
                G = c.G / 255.0;
                B = c.B / 255.0;
            }
            public double R { get { return channels[0]; } set { channels[0] = value; } }
            public double G { get { return channels[1]; } set { channels[1] = value; } }
            public double B { get { return channels[2]; } set { channels[2] = value; } }
            public double[] Channels { get { return channels; } }
            public double MinChannelValue { get { return Channels[MinChannel]; } }
            public double MaxChannelValue { get { return Channels[MaxChannel]; } }
            public double MidChannelValue { get { return Channels[MidChannel]; } }

            /// <summary>
            /// Ties go to the later channel, so for R = G = B this returns 2, while MinChannel
            /// returns 0 on ties. The two therefore differ even for a gray.
            /// </summary>
            public int MaxChannel {
                get {
                    if(Channels[0] > Channels[1]) {
                        if(Channels[0] > Channels[2]) return 0; else return 2;
                    } else {
                        if(Channels[1] > Channels[2]) return 1; else return 2;
                    }
                }
            }
            public int MinChannel {
                get {
                    if(Channels[0] <= Channels[1]) {
                        if(Channels[0] <= Channels[2]) return 0; else return 2;
                    } else {
                        if(Channels[1] <= Channels[2]) return 1; else return 2;
                    }
                }
            }
            /// <summary>
            /// The three indices sum to 3, so the remaining one is 3 minus min and max; min 0 with
            /// max 2 gives 1. The result is clamped at 0.
            /// </summary>
            public int MidChannel { get { return Math.Max(3 - MinChannel - MaxChannel, 0); } }

            public void AssignColor(ColorF c) {
                R = c.R;
                G = c.G;
                B = c.B;
            }
            /// <summary>
            /// Channels are truncated, not rounded, so 0.999 becomes 254. Alpha is always 255.
            /// </summary>
            public Color ToColor() {
                return Color.FromArgb(255, (int)(R * 255), (int)(G * 255), (int)(B * 255));
            }
            double[] channels = new double[3];
        }
        static SkinImageColorizer defaultSkinImageColorizer;
        /// <summary>
        /// A quadratic curve through (baseVal, newVal) that reaches 0 at val 0 and 1 at val 1,
        /// scaled to 0..255. For example, with newVal 0.5 and baseVal 0.5, val 0 gives 0.5 - 2 *
        /// 0.25 = 0, and val 1 gives 0.5 + 2 * 0.25 = 1, so 255.
        /// </summary>
        public static int CalcChannelValue(float newVal, float baseVal, float val) {
            if(val < baseVal)
                return (int)((newVal - newVal / (baseVal * baseVal) * (val - baseVal) * (val - baseVal)) * 255.0f);
            else
                return (int)((newVal + (1.0f - newVal) / ((1.0f - baseVal) * (1.0f - baseVal)) * (val - baseVal) * (val - baseVal)) * 255.0f);
        }
        /// <summary>
        /// Weighted luminosity whose weights sum to 1, so a gray keeps its own value. Pure green
        /// gives 0.59.
        /// </summary>
        static double Lum(ColorF c) {
            return 0.3 * c.R + 0.59 * c.G + 0.11 * c.B;
        }
        /// <summary>
        /// Shifts all three channels by the same amount so the luminosity becomes l, then clips
        /// into range. For example, (0.2, 0.4, 0.6) has Lum 0.362; a target of 0.5 adds 0.138,
        /// giving (0.338, 0.538, 0.738).
        /// </summary>
        static ColorF SetLum(ColorF c, double l) {
            double d = l - Lum(c);
            ColorF c1 = new ColorF();
            c1.AssignColor(c);
            c1.R += d;
            c1.G += d;
            c1.B += d;
            return ClipColor(c1);
        }
        /// <summary>
        /// Pulls channels toward the luminosity so they fit into 0..1 while l stays the same. For
        /// example, (1.2, 0.2, 0.2) has l 0.5; it becomes R = 0.5 + 0.7 * 0.5 / 0.7 = 1.0 and G = B
        /// = 0.5 - 0.3 * 0.5 / 0.7 ≈ 0.286.
        /// </summary>
        static ColorF ClipColor(ColorF c) {
            double l = Lum(c);
            double minChannelVal = c.MinChannelValue;
            double maxChannelVal = c.MaxChannelValue;
            ColorF res = new ColorF();
            res.AssignColor(c);
            if(minChannelVal < 0) {
                res.R = l + ((c.R - l) * l) / (l - minChannelVal);
                res.G = l + ((c.G - l) * l) / (l - minChannelVal);
                res.B = l + ((c.B - l) * l) / (l - minChannelVal);
            }
            // This branch reads the original c, so when both limits are exceeded its values
            // replace those of the branch above.
            if(maxChannelVal > 1) {
                res.R = l + ((c.R - l) * (1 - l)) / (maxChannelVal - l);
                res.G = l + ((c.G - l) * (1 - l)) / (maxChannelVal - l);
                res.B = l + ((c.B - l) * (1 - l)) / (maxChannelVal - l);
            }
            return res;
        }
        /// <summary>
        /// Saturation here is the spread between the largest and smallest channel.
        /// </summary>
        static double Sat(ColorF c) {
            return c.MaxChannelValue - c.MinChannelValue;
        }
        /// <summary>
        /// For a non-gray color, the max channel becomes s, the min becomes 0, and the middle keeps
        /// its relative position. For example, (0.2, 0.5, 0.6) with s 0.8 gives mid (0.5 - 0.2) *
        /// 0.8 / 0.4 = 0.6, so the result is (0, 0.6, 0.8).
        /// </summary>
        static ColorF SetSat(ColorF c, double s) {
            double minChannelVal = c.MinChannelValue;
            double maxChannelVal = c.MaxChannelValue;
            double midChannelVal = c.MidChannelValue;
            int minChannel = c.MinChannel;
            int maxChannel = c.MaxChannel;
            int midChannel = c.MidChannel;
            ColorF res = new ColorF();
            res.AssignColor(c);
            if(maxChannelVal > minChannelVal) {
                res.Channels[midChannel] = ((midChannelVal - minChannelVal) * s) / (maxChannelVal - minChannelVal);
                res.Channels[maxChannel] = s;
            }
            else {
                res.Channels[midChannel] = c.Channels[maxChannel] = 0;
            }
            res.Channels[minChannel] = 0;
            return res;
        }
        /// <summary>
        /// The first step gives the mask's hue with the pixel's saturation and luminosity. The
        /// result's HSB brightness and saturation are then multiplied by the mask's own, and the
        /// pixel's alpha is kept. A mask brightness of 0.5 halves the brightness of the result.
        /// </summary>
        protected virtual Color ConvertColorByHueCore(Color color, Color maskColor) {
            ColorF c = ColorF.FromColor(color);
            ColorF m = ColorF.FromColor(maskColor);
            ColorF cr = SetLum(SetSat(m, Sat(c)), Lum(c));
            Color c1 = cr.ToColor();

            HueSatBright hsbResult = new HueSatBright(c1);
            HueSatBright mask = new HueSatBright(maskColor);

            double brigh = hsbResult.Brightness * mask.Brightness;
            double sat = hsbResult.Saturation * mask.Saturation;
            HueSatBright targetBrighterResult = new HueSatBright(hsbResult.Hue, sat, brigh);
            return Color.FromArgb(color.A, targetBrighterResult.AsRGB);
        }
        /// <summary>
        /// Static entry points delegate to Default, so replacing Default changes every conversion
        /// made through them.
        /// </summary>
        public static Color ConvertColorByHue(Color color, Color maskColor) {
            return Default.ConvertColorByHueCore(color, maskColor);
        }
        /// <summary>
        /// Default, Hue and Hue2 take the hue path; SmartBlending takes smart blending;
        /// ColorAndHue, Color2 and any other value take the color path. The static forms called
        /// here go back through Default rather than this instance.
        /// </summary>
        protected virtual Color ConvertColorCore(Color color, Color maskColor, SkinColorizationMode colorizationMode) {
            switch(colorizationMode) {
                case SkinColorizationMode.Default:
                case SkinColorizationMode.Hue:
                case SkinColorizationMode.Hue2:
                    return ConvertColorByHue(color, maskColor);
                case SkinColorizationMode.SmartBlending:
                    return ColorsSmartBlending(color, maskColor);
                case SkinColorizationMode.ColorAndHue:
                case SkinColorizationMode.Color2:
                default:
                    return ConvertColorByColor(color, maskColor);
            }
        }
        public static Color ConvertColor(Color color, Color maskColor, SkinColorizationMode colorizationMode) {
            return Default.ConvertColorCore(color, maskColor, colorizationMode);
        }
        /// <summary>
        /// Each RGB channel is multiplied by the mask's and divided by 255. For example, 200 with
        /// 128 gives 100.39, truncated to 100. The color's alpha is kept and the mask's alpha is
        /// ignored.
        /// </summary>
        public static Color MultiplyColors(Color color, Color maskColor) {
            return Color.FromArgb(MultiplyArgbColors(color.ToArgb(), maskColor.ToArgb()));
        }
        static int MultiplyArgbColors(int color, int maskColor) {
            var A = (byte)((color >> 24) & 0xFF);
            double R = ((color >> 16) & 0xFF);
            double G = ((color >> 8) & 0xFF);
            double B = ((color) & 0xFF);

            double maskR = ((maskColor >> 16) & 0xFF);
            double maskG = ((maskColor >> 8) & 0xFF);
            double maskB = ((maskColor) & 0xFF);

            byte r = (byte)ConvertChannel(maskR, R);
            byte g = (byte)ConvertChannel(maskG, G);
            byte b = (byte)ConvertChannel(maskB, B);
            return (int)((((((uint)r << 16) | ((uint)g << 8)) | b) | ((uint)A << 24)) & 0xFFFFFFFF);
        }
        static int ConvertChannel(double color, double value) {
            return (int)((color * value) / 255);
        }
        /// <summary>
        /// Samples one-pixel lines along a rectangle inset about a quarter of the width and height
        /// from the edges, in four passes: top, right, bottom and left. Each pixel is counted as
        /// dark or light by CheckDarkColor, and the method returns true when dark samples outnumber
        /// light ones. On an 8x8 image the first pass reads x 2 to 5 at y 2.
        /// </summary>
        public static bool CheckDarkSkinImage(Image img) {
            Bitmap btmap = img as Bitmap;
            ulong countDark = 0;
            ulong countLight = 0;
            int withImgStep = 1;
            int wStep = btmap.Width / 4;
            int hStep = btmap.Height / 4;
            int indexI = hStep;
            int indexMaxH = hStep + withImgStep;
            int indexMaxW = btmap.Width - wStep;
            Color pixelToCheck;
            bool changeCondition = false;
            int is90Deg = 0;
            for(int i = wStep; i < indexMaxW; i++) {
                for(int j = indexI; j < indexMaxH; j++) {
                    int index1 = Math.Abs(i);
                    int index2 = Math.Abs(j);
                    pixelToCheck = changeCondition ? btmap.GetPixel(index2, index1) : btmap.GetPixel(index1, index2);

                    if(CheckDarkColor(pixelToCheck))
                        countDark++;
                    else
                        countLight++;
                }
                // At the end of each pass, the bounds and start index are reset. Negative starts
                // combined with Math.Abs walk the later passes backwards, and changeCondition
                // swaps x and y so rows and columns alternate. The loop breaks when the fourth
                // pass ends.
                if(i == indexMaxW - 1) {
                    indexI = i;
                    if(is90Deg == 0) {
                        indexMaxW = btmap.Height - hStep;
                        indexMaxH = btmap.Width - wStep;
                        i = -hStep;
                    }
                    if(is90Deg == 1) {
                        indexMaxW = -wStep;
                        indexMaxH = btmap.Height - hStep;
                        i = -(btmap.Width - wStep);
                    }
                    if(is90Deg == 2) {
                        indexMaxW = -hStep;
                        indexMaxH = -wStep;
                        i = -(btmap.Height - hStep);
                    }
                    if(is90Deg > 2)
                        break;
                    changeCondition = !changeCondition;
                    is90Deg++;
                }
            }
            return countDark > countLight;
        }
        /// <summary>
        /// HSL lightness is rounded to one decimal before comparing. A lightness of 0.74 rounds to
        /// 0.7 and fails; 0.76 rounds to 0.8 and passes.
        /// </summary>
        public static bool CheckColor(Color color) {
            HueSatLight hsbTintColor = DevExpress.Utils.Colors.ColorConverter.FromColor(color);
            return Math.Round(hsbTintColor.Lightness, 1) > 0.7;
        }
        /// <summary>
        /// Dark means all three channels are below 120. For example, (100, 100, 130) is not dark.
        /// </summary>
        public static bool CheckDarkColor(Color color) {
            int colorARGB = color.ToArgb();
            double R = ((colorARGB >> 16) & 0xFF);
            double G = ((colorARGB >> 8) & 0xFF);
            double B = ((colorARGB) & 0xFF);
            return R < 120 & G < 120 & B < 120;
        }
        /// <summary>
        /// Moves the mask color to the pixel's luminosity and keeps the pixel's alpha. For example,
        /// a pure red mask over gray 0.5 becomes (1.2, 0.2, 0.2), clips to (1.0, 0.286, 0.286), and
        /// ends as (255, 72, 72) after truncation.
        /// </summary>
        protected virtual Color ConvertColorByColorCore(Color color, Color maskColor) {
            ColorF c = ColorF.FromColor(color);
            ColorF m = ColorF.FromColor(maskColor);
            ColorF cr = SetLum(m, Lum(c));
            HueSatBright targetBrighterResult = new HueSatBright(cr.ToColor());
            return Color.FromArgb(color.A, targetBrighterResult.AsRGB);
        }
        public static Color ConvertColorByColor(Color color, Color maskColor) {
            return Default.ConvertColorByColorCore(color, maskColor);
        }
        /// <summary>
        /// Int overload for the per-pixel loops that work on raw ARGB values.
        /// </summary>
        static int ConvertColorByColor(int color, int maskColor) {
            return ConvertColorByColor(Color.FromArgb(color), Color.FromArgb(maskColor)).ToArgb();
        }
        /// <summary>
        /// Copies the image into a 32bpp ARGB bitmap and measures its average lightness once. Each
        /// pixel is then multiplied by the mask when that lightness is at least 0.7, or
        /// luminosity-mapped otherwise. Both paths keep each pixel's alpha.
        /// </summary>
        public static Image GetSmartColorizedImage(Image image, Color color) {
            if(image == null) return null;
            Image img2 = image;
            Bitmap newImage = null;
            Int32 w = img2.Width;
            Int32 h = img2.Height;
            newImage = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            SkinCounters.CreateBitmap++;
            SkinCounters.CreateBitmapMemSize += newImage.Width * newImage.Height * 4;
            newImage.SetResolution(img2.HorizontalResolution, img2.VerticalResolution);

            using(Graphics gr = Graphics.FromImage(newImage)) {
                gr.DrawImageUnscaled(img2, 0, 0);
                SkinCounters.DrawBitmapUnscaledCounter++;
            }

            double lightness = CalcLightness(img2);
            BitmapData btmpData = newImage.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, newImage.PixelFormat);
            int argbColor = color.ToArgb();
            try {
                Int32 argb;
                Int32 ptr = 0;
                // At 32 bits per pixel each row is exactly w * 4 bytes, so the pixels are walked
                // as one run of w * h ints.
                for(int i = 0; i < w * h; i++) {
                    argb = NativeMethods.ReadInt32(btmpData.Scan0, ptr);
                    argb = lightness >= 0.7 ? MultiplyArgbColors(argb, argbColor) : ConvertColorByColor(argb, argbColor);
                    NativeMethods.WriteInt32(btmpData.Scan0, ptr, argb);
                    ptr = ptr + 4;
                }
            }
            finally {
                newImage.UnlockBits(btmpData);
            }
            return newImage;
        }
        /// <summary>
        /// Averages HSL lightness, (max + min) / 2, over a half-size copy of the image and rounds
        /// the result to one decimal. Full size is used when either side is 2 pixels or less. An
        /// orange pixel (255, 128, 0) contributes (1 + 0) / 2 = 0.5; alpha is ignored.
        /// </summary>
        static double CalcLightness(Image sourceImage) {
            int step = 2;
            Int32 w = sourceImage.Width;
            Int32 h = sourceImage.Height;
            if(sourceImage.Width <= step || sourceImage.Height <= step) {
                step = 1;
            }
            Bitmap newImage = new Bitmap(w / step, h / step, PixelFormat.Format32bppArgb);
            using(Graphics gr = Graphics.FromImage(newImage)) {
                gr.DrawImage(sourceImage, new Rectangle(0, 0, w / step, h / step),
                                          new Rectangle(0, 0, w, h), GraphicsUnit.Pixel);
                SkinCounters.DrawBitmapCounter++;
            }
            BitmapData btmpData = newImage.LockBits(new Rectangle(0, 0, w / step, h / step), ImageLockMode.ReadWrite, newImage.PixelFormat);
            double calculatedLightness = 0;
            try {
                Int32 argb;
                Int32 ptr = 0;
                int pixelCount = (w / step) * (h / step);
                for(int i = 0; i < pixelCount; i++) {
                    argb = NativeMethods.ReadInt32(btmpData.Scan0, ptr);
                    Color c = Color.FromArgb(argb);
                    double R = (double)c.R / 255.0;
                    double G = (double)c.G / 255.0;
                    double B = (double)c.B / 255.0;
                    double min2, max2 = Math.Max(R, G);
                    min2 = Math.Min(R, G);
                    max2 = Math.Max(max2, B);
                    min2 = Math.Min(min2, B);
                    calculatedLightness += (min2 + max2) / 2.0;
                    ptr = ptr + 4;
                }
                calculatedLightness = calculatedLightness / pixelCount;
            }
            finally {
                newImage.UnlockBits(btmpData);
                newImage.Dispose();
            }
            return Math.Round(calculatedLightness, 1);
        }
        /// <summary>
        /// The choice rests on each color's own lightness through CheckColor, unlike
        /// GetSmartColorizedImage, which uses one lightness for the whole image.
        /// </summary>
        public static int ColorsSmartBlending(int argb, int maskArgb) {
            Color tintedColor = Color.FromArgb(argb);
            return CheckColor(tintedColor) ? MultiplyArgbColors(argb, maskArgb) : ConvertColorByColor(argb, maskArgb);
        }
        public static Color ColorsSmartBlending(Color color, Color maskColor) {
            return Color.FromArgb(ColorsSmartBlending(color.ToArgb(), maskColor.ToArgb()));
        }
        /// <summary>
        /// Returns the input unchanged for an Empty or Transparent mask, for a non-Bitmap image and
        /// for a GIF. Otherwise it colorizes the bitmap returned by GetColoredImageCore, so the
        /// input bitmap itself is not written.
        /// </summary>
        public static Image GetColoredImage(Image image, Color color, SkinColorizationMode colorizationMode) {
            if(color == Color.Empty || color == Color.Transparent) return image;
            Bitmap bitmap = image as Bitmap;
            if(bitmap == null || ImageFormat.Gif.Equals(bitmap.RawFormat)) return image;
            bitmap = GetColoredImageCore(bitmap);
            ColorizeImageCore(color, colorizationMode, bitmap);
            return bitmap;
        }
        [SecuritySafeCritical]
        static void ColorizeImageCore(Color color, SkinColorizationMode colorizationMode, Bitmap img) {
            Color originalColor = Color.Empty;
            BitmapData data = img.LockBits(new Rectangle(Point.Empty, img.Size), ImageLockMode.ReadWrite, img.PixelFormat);
            IntPtr data0 = data.Scan0;
            // Despite its name, this holds the value from CalcBytesPerPixel, which serves as the
            // byte step per pixel; 3 selects the byte-wise path.
            int bitsPerPixel = SolidColorHelper.CalcBytesPerPixel(img.PixelFormat);
            for(int i = 0; i < data.Height; i++) {
                int stride = i * data.Stride;
                for(int j = 0; j < data.Width; j++) {
                    // The 3-byte path reads the bytes as B, G, R. The 4-byte path writes the whole
                    // converted ARGB value back, including alpha.
                    if(bitsPerPixel == 3) {
                        byte pixB = Marshal.ReadByte(data0, stride);
                        byte pixG = Marshal.ReadByte(data0, stride + 1);
                        byte pixR = Marshal.ReadByte(data0, stride + 2);
                        originalColor = Color.FromArgb(255, pixR, pixG, pixB);
                        Color c = ConvertColor(originalColor, color, colorizationMode);
                        Marshal.WriteByte(data0, stride, c.B);
                        Marshal.WriteByte(data0, stride + 1, c.G);
                        Marshal.WriteByte(data0, stride + 2, c.R);
                    }
                    else {
                        int rgbE = Marshal.ReadInt32(data0, stride);
                        originalColor = Color.FromArgb(rgbE);
                        Color c = ConvertColor(originalColor, color, colorizationMode);
                        Marshal.WriteInt32(data0, stride, c.ToArgb());
                    }
                    stride += bitsPerPixel;
                }
            }
            img.UnlockBits(data);
        }
        /// <summary>
        /// Formats other than 32bpp ARGB and 24bpp RGB are redrawn onto a transparent 32bpp ARGB
        /// bitmap with the same size and resolution. Those two formats are cloned with
        /// Bitmap.Clone, so callers always get a new bitmap.
        /// </summary>
        public static Bitmap GetColoredImageCore(Bitmap img) {
            if(img.PixelFormat != PixelFormat.Format32bppArgb && img.PixelFormat != PixelFormat.Format24bppRgb) {
                Bitmap res = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppArgb);
                SkinCounters.CreateBitmap++;
                SkinCounters.CreateBitmapMemSize += res.Width * res.Height * 4;
                res.SetResolution(img.HorizontalResolution, img.VerticalResolution);
                using(Graphics gr = Graphics.FromImage(res)) {
                    gr.Clear(Color.Transparent);
                    gr.DrawImage(img, Point.Empty);
                    SkinCounters.DrawBitmapCounter++;
                }
                return res;
            } else {
                SkinCounters.DisposeBitmapCounter++;
                return img = (Bitmap)img.Clone();
            }
        }
        /// <summary>
        /// Created on first read. The setter ignores null, so this never returns null.
        /// </summary>
        public static SkinImageColorizer Default {
            get {
                if(defaultSkinImageColorizer == null)
                    defaultSkinImageColorizer = new SkinImageColorizer();
                return defaultSkinImageColorizer;
            }
            set {
                if(value == null || defaultSkinImageColorizer == value) return;
                defaultSkinImageColorizer = value;
            }
        }
        /// <summary>
        /// A non-empty current name overrides the base name in ActiveSchemeName. Setting it does
        /// not notify UserLookAndFeel.
        /// </summary>
        public static void SetColorScheme(string name) {
            currentSchemeName = name;
        }
        public static string ActiveSchemeName {
            get {
                if(currentSchemeName != string.Empty) return currentSchemeName;
                return baseSchemeName;
            }
            // Only a change to the base name triggers OnStyleChanged on the default look and feel.
            set {
                if(baseSchemeName == value) return;
                baseSchemeName = value;
                UserLookAndFeel.Default.OnStyleChanged();
            }
        }
    }    
}
