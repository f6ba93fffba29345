// Stand-in for the Gma.QrCodeNet library (not served): draws a BitMatrix with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    public enum QuietZoneModules
    {
        Zero = 0,
        Two = 2,
        Four = 4
    }

    public class DrawingSize
    {
        public DrawingSize(int moduleSize, int codeWidth, QuietZoneModules quietZone)
        {
            ModuleSize = moduleSize;
            CodeWidth = codeWidth;
            QuietZoneModules = quietZone;
        }

        public int ModuleSize { get; private set; }
        public int CodeWidth { get; private set; }
        public QuietZoneModules QuietZoneModules { get; private set; }
    }

    /// <summary>
    /// A code drawn in a square of a fixed width: the module size is the width divided by the
    /// modules plus both quiet zones, at least one pixel.
    /// </summary>
    public class FixedCodeSize
    {
        public FixedCodeSize(int qrCodeWidth, QuietZoneModules quietZone)
        {
            QrCodeWidth = qrCodeWidth;
            QuietZoneModules = quietZone;
        }

        public int QrCodeWidth { get; private set; }
        public QuietZoneModules QuietZoneModules { get; private set; }

        public DrawingSize GetSize(int matrixWidth)
        {
            var moduleSize = Math.Max(1, QrCodeWidth / (matrixWidth + 2 * (int)QuietZoneModules));
            return new DrawingSize(moduleSize, QrCodeWidth, QuietZoneModules);
        }
    }

    public class GraphicsRenderer
    {
        private readonly FixedCodeSize _size;
        private readonly Brush _darkBrush;
        private readonly Brush _lightBrush;

        public GraphicsRenderer(FixedCodeSize size, Brush darkBrush, Brush lightBrush)
        {
            _size = size;
            _darkBrush = darkBrush;
            _lightBrush = lightBrush;
        }

        public void WriteToStream(BitMatrix matrix, ImageFormat imageFormat, Stream stream)
        {
            var width = matrix == null ? 21 : matrix.Width;
            var ds = _size.GetSize(width);
            var offset = (ds.CodeWidth - ds.ModuleSize * width) / 2;
            using (var bitmap = new Bitmap(ds.CodeWidth, ds.CodeWidth))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.FillRectangle(_lightBrush, 0, 0, ds.CodeWidth, ds.CodeWidth);
                    if (matrix != null)
                        for (var x = 0; x < width; x++)
                            for (var y = 0; y < width; y++)
                                if (matrix[x, y])
                                    g.FillRectangle(_darkBrush, offset + x * ds.ModuleSize, offset + y * ds.ModuleSize, ds.ModuleSize, ds.ModuleSize);
                }
                bitmap.Save(stream, imageFormat);
            }
        }
    }
}
