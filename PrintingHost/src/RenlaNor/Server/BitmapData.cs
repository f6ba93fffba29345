using System.Collections;

namespace RenlaNor.Server
{
    /// <summary>
    /// A monochrome image for the ESC/POS printer: one dot per pixel, row by row.
    /// </summary>
    public class BitmapData
    {
        public BitArray Dots { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
    }
}
