/*
 * Declares the QrImageFormat enum: six image formats followed by NoGenerar.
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
