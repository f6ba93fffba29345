/*
 * Lists the image formats a QR image can take, plus NoGenerar.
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
        NoGenerar
    }
}
