/*
 * Six image formats for QR output, plus the NoGenerar option.
 */
namespace Cylarix.LibUcfe
{
    public enum QrImageFormat
    {
        Bmp,
        Jpeg,
        Png,
        Gif,
        Tiff,
        Wmf,
        NoGenerar,
    }
}
