/*
 * Adds rendering entry points to SvgImage. Each one builds an SvgBitmap from the image and
 * delegates to its matching Render or RenderToGraphics overload, forwarding the palette, the size
 * or scale, and the speed and cache options.
 */
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Design;
using System.Drawing;
using System.Security.Cryptography;

namespace DevExpress.Utils.Svg
{
    public static class SvgImageExtension
    {
        /// <summary>
        /// Scales by the default DPI factor rather than a caller-supplied one, and leaves both
        /// options at Default.
        /// </summary>
        public static Image Render(this SvgImage @this, ISvgPaletteProvider palette)
        {
            float dpiScaleFactor = DpiProvider.Default.DpiScaleFactor;
            return SvgBitmap.Create(@this).Render(palette, dpiScaleFactor, DefaultBoolean.Default, DefaultBoolean.Default);
        }

        public static Image Render(this SvgImage @this, Size imageSize, ISvgPaletteProvider paletteProvider, DefaultBoolean useHighSpeedRendering = DefaultBoolean.Default, DefaultBoolean allowCache = DefaultBoolean.Default)
        {
            return SvgBitmap.Create(@this).Render(imageSize, paletteProvider, useHighSpeedRendering, allowCache);
        }

        public static Image Render(this SvgImage @this, ISvgPaletteProvider paletteProvider, double scaleFactor, DefaultBoolean useHighSpeedRendering = DefaultBoolean.Default, DefaultBoolean allowCache = DefaultBoolean.Default)
        {
            return SvgBitmap.Create(@this).Render(paletteProvider, scaleFactor, useHighSpeedRendering, allowCache);
        }

        /// <summary>
        /// Draws directly onto the given Graphics, with no palette and a scale of 1 unless told
        /// otherwise.
        /// </summary>
        public static void RenderToGraphics(this SvgImage @this, Graphics g, ISvgPaletteProvider paletteProvider = null, double scaleFactor = 1)
        {
            SvgBitmap.Create(@this).RenderToGraphics(g, paletteProvider, scaleFactor, DefaultBoolean.Default);
        }
    }
}
