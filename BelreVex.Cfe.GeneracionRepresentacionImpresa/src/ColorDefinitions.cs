/*
 * Holds four color settings as strings: background, foreground, font and separator.
 */
namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    public class ColorDefinitions
    {
        public string BackgroundColor { get; set; }

        public string ForegroundColor { get; set; }

        public string FontColor { get; set; }

        public string SeparatorColor { get; set; }
    }
}
